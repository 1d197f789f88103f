/*
 * Serializable settings for one wanted level: bounty, jail time and prison flags.
 */
using System;

[Serializable]
public class WantedLevel
{
    public int bounty;
    public float jailTime;
    public bool hungAfterJailTime;
    public bool freeableFromPrison;

    public override string ToString()
    {
        // For example, jailTime 30 and bounty 100 give "30secs: 100 Bounty".
        return (jailTime + "secs: " + bounty + " Bounty");
    }
}
