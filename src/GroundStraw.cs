/*
 * A ground object that adds no behaviour or data beyond GroundObject.
 */
using UnityEngine;

public class GroundStraw : GroundObject
{

}
