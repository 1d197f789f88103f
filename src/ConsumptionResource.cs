/*
 * Serializable settings that pair a GameResource with flags for how it is consumed: who may
 * transport it, whether it is handed out on arrival, and when or from where it may be fetched.
 */
using UnityEngine;

[System.Serializable]
public class ConsumptionResource
{
    // Damit man definieren kann welche Resource das Consumption Gut sein soll
	public GameResource resource;

	[Tooltip("Only Inhabitants can transport this good)")]
	public bool onlyTransportByInhabitants;

	[Tooltip("Distribute the comsumption goods right after the arriving at this building")]
	public bool forDistribution;

	[Tooltip("Get this resource only from distributers (marked as Distribute Consumption Goods)")]
	public bool getOnlyFromDistributer = false;
	
	[Tooltip("Get this resource only when freetime")]
	public bool getOnlyWhenFreetime;
}
