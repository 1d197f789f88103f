/*
 * Once the church is finished, it rings a bell at hours 12 and 24, checked once a second from
 * placement. bellRinged stops a second ring in the same hour, and bellIsRinging tracks whether a
 * fade is still due. The sound fades out over 10 after more than 10 checks, and it fades and the
 * bell rearms once the hour passes. Despawn fades any playing bell and stops the checks.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Church : Building {
    /// <summary>
    /// Counts the one-second checks since the bell started ringing.
    /// </summary>
    float ringTime = 0;

    bool bellIsRinging = false, bellRinged = false;

    public override void OnPlaced() {
        base.OnPlaced();
        // Reset so that each placement starts with the bell armed.
        bellRinged = bellIsRinging = false;
        InvokeRepeating("CheckBellSound", 1, 1);
    }

    void CheckBellSound() {
        if (!Unfinished && (GameWeather.Instance.hourCounter == 12 || GameWeather.Instance.hourCounter == 24)) {
            if (bellRinged == false) {
                MasterAudio.PlaySound3DAtTransformAndForget("churchbell", CachedTransform);
                bellIsRinging = true;
                bellRinged = true;
                ringTime = 0;
            }
            else {
                ringTime++;
                // ringTime passes 10 on the eleventh check after the ring, about eleven seconds
                // in.
                if (bellIsRinging && ringTime > 10) {
                    MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "churchbell", 10);
                    bellIsRinging = false;
                }
            }
        } else {
            if (MasterAudio.IsTransformPlayingSoundGroup("churchbell", CachedTransform)) {
                MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "churchbell", 10);
                bellIsRinging = false;
            }
            // Rearms the bell for the next ringing hour.
            bellRinged = false;
        }
    }

    protected override void OnDespawned() {
        if (MasterAudio.IsTransformPlayingSoundGroup("churchbell", CachedTransform)) {
            MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "churchbell", 10);
            bellIsRinging = false;
        }
        bellRinged = false;
        CancelInvoke("CheckBellSound");
        base.OnDespawned();
    }
}
