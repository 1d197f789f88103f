/*
 * Holds one faction's state: a mood clamped to 0..1, modifiers for its requests, and a main entity
 * such as a camp. Its member checks scan the shared GameCreatures.Humans list by partyId. Those
 * scans find a living leader, tell whether every member is gone, or tell whether a member occupies
 * a position at mainEntity. That last check, together with a cooldown from GameParties, gates
 * CanGenerateRequest. GamePartyRequest records a request with its in-game start time and reports
 * the time left against GameParties.Instance.requestDuration.
 */
using UnityEngine;

public class GameParty {
    public int id;
    public string partyName;
    public GamePartyType type;
    public GameEntity mainEntity;//Camp, Settlement...
    public PartyAttitude attitude;
    public float tributeMultiplier;
    public float moodReduceValue;
    /// <summary>
    /// Backing field that is written only through Mood, so it always stays within 0..1.
    /// </summary>
    private float mood;
    public float lastRequestTime;

    public float requestDeniedModifier = -1f;
    public float requestGrantedModifier = 1f;

    public float requestTimeModifier = 1f;
    public float requestMoneyModifier = 1f;
    public float requestGoodsModifier = 1f;
    public float requestGoodAmountModifier = 1f;

    public GameParty(string name, GamePartyType type, float startMood) {
        this.partyName = name;
        this.type = type;
        // Goes through the property so startMood is clamped; for example, 1.4 is stored as 1.
        this.Mood = startMood;
    }

    public float Mood {
        get{ return mood; }
        set { 
            mood = value; 
            mood = Mathf.Clamp( mood, 0f, 1f); 
        }
    }

    public float MoodNormalized {
        get{            
            // With Mood in 0..1 this yields 1 down to about 0.667; for example, Mood 0.6 gives 1 -
            // 0.2 = 0.8.
            return 1f - ((Mood)/3f);
        }
    }

    public float MoodRefuseNormalized {
        get {            
            // Adds the denied modifier, clamps to 0..5, divides by 5 and inverts; with the default
            // -1, Mood 0.6 becomes -0.4, clamps to 0, and yields 1.
            return 1f - (Mathf.Clamp(Mood + requestDeniedModifier, 0f, 5f) / 5f);
        }
    }

    public float MoodAcceptNormalized {
        get {            
            // With the default granted modifier of 1, Mood 0.6 gives 1.6 / 5 = 0.32, so the result
            // is 0.68.
            return 1f - (Mathf.Clamp(Mood + requestGrantedModifier, 0f, 5f) / 5f);
        }
    }
        
    public bool CanGenerateRequest {
        get {
            // A request is possible only while some member stands at mainEntity.
            if(!OneMemberInCamp)
                return false;
            // A lastRequestTime of 0 counts as never requested, so the first request needs no
            // cooldown.
            if(lastRequestTime == 0f)
                return true;
                                      
            // The cooldown is scaled by requestTimeModifier; with a cooldown of 120, a modifier of
            // 1.5 and a last request at 100, requests are allowed from game time 280 on.
            if((lastRequestTime + (GameParties.Instance.requestCooldown * requestTimeModifier)) <= GameManager.InGameTimeGone)
                return true;
            else
                return false;
        }
    }
        
        /// <summary>
        /// Returns the first human in GameCreatures.Humans order with this party id that is neither
        /// dead nor despawned, or null if there is none.
        /// </summary>
        public Human Leader {
            get {
                foreach (Human human in GameCreatures.Humans) {
                    if (human.partyId != id) {
                        continue;
                    }
                    if(human.partyId == id && !human.IsDead && !human.IsDespawned) {
                        return human;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True when no human of this party is alive and spawned, which includes a party that has
        /// no humans at all.
        /// </summary>
        public bool MembersDead {
            get {
                foreach (Human human in GameCreatures.Humans) {
                    if (human.partyId != id) {
                        continue;
                    }
                    if(human.partyId == id && !human.IsDead && !human.IsDespawned) {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Unlike Leader and MembersDead, this check does not skip dead or despawned humans.
        /// </summary>
        public bool OneMemberInCamp {
            get {
                foreach (Human human in GameCreatures.Humans) {
                    if (human.partyId != id) {
                        continue;
                    }
                    if(human.HasOccupiePositionOnPoint && human.occupiePosition.entity == mainEntity ){
                        return true;
                    }
                }
                return false;
            }
        }
        
        /// <summary>
        /// Non-Indian parties never trade, and an Indian camp needs a campSize above 1; the cast
        /// requires an Indian party's mainEntity to be an IndianCampfire.
        /// </summary>
        public bool CanTrade {
            get {
                if(type != GamePartyType.Indian)
                    return false;
                IndianCampfire entity = (IndianCampfire)mainEntity;
                if(entity.campSize <= 1)
                    return false;
                return true;
            }
        }
        
        /// <summary>
        /// Null for non-Indian parties; for Indian parties it is the campfire's warehouse, under
        /// the same cast as CanTrade.
        /// </summary>
        public Warehouse Warehouse {
            get {
                if(type != GamePartyType.Indian)
                    return null;
                IndianCampfire entity = (IndianCampfire)mainEntity;
                return entity.Warehouse;
            }
        }

    public void PlayerTerritoryIncreased() {
        if (type != GamePartyType.Indian) {
            return;
        }
        // The request is queued only when the party has none pending and its own cooldown key is
        // free; the 300-second cooldown is set before the request is added.
        if (!GameParties.PartyHasRequest(this) && !GameMessages.OnCooldown("i_ter_incr"+this.id)) {
            GameMessages.SetCooldown("i_ter_incr"+this.id, 300f);
            GameParties.AddRequest(this, "request/messages/indian/territory_increased");
        }
        // Mood drops even when no request was queued, and the setter stops it at 0.
        Mood -= 0.1f;
    }

    public bool PartyInRange(Vector3 position) {
        if (mainEntity == null) {
            return false;
        }

        // Tests the world position's x and z, the ground plane, against mainEntity's border
        // polygon.
        if (!GameUtils.PolygonUtils.IsPointInPolygon(new Vector2(position.x, position.z), mainEntity.BorderPoints)) {
            return false;
        }

        return true;
    }
}

public class GamePartyRequest {
    public GameParty fromParty;
    public string message;
    public float requestedAtTime;

    public GamePartyRequest(GameParty fromP, float atTime, string msg) {
        fromParty = fromP;
        message = msg;
        requestedAtTime = atTime;
    }   

    public float TimeLeft {
        get {
            // requestDuration minus the elapsed game time, floored at 0 so an expired request
            // reports 0.
            float timeleft = GameParties.Instance.requestDuration-(GameManager.InGameTimeGone - requestedAtTime);
            return timeleft < 0? 0 : timeleft;
        }
    }
    
    public string TimeLeftString {
        get {             
            // Only minutes and seconds are formatted; for example, 125 seconds gives "02:05".
            System.TimeSpan t = System.TimeSpan.FromSeconds( TimeLeft );
            return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        }
    }
}
