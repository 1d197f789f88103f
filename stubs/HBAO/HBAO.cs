// Stand-in for HBAO (horizon-based ambient occlusion): a camera effect switched on and off; nothing is drawn.
using UnityEngine;

public class HBAO : MonoBehaviour
{
}
