/*
 * Runtime pairing of a job item template with its spawned object. The entity type is copied from
 * the template at construction.
 */
using UnityEngine;

public class HumanJobItem {
	public EntityType entityType;
	public HumanJobItemTemplate itemTemplate;
	public GameObject go;

	public HumanJobItem(HumanJobItemTemplate template, GameObject entityGo) {
		itemTemplate = template;

		entityType = template.entityType;
		go = entityGo;
	}
}
