// Stand-in for NGUI's UIButtonKeys (Tasharen NGUI 3.x, global namespace): marks a control reachable by
// keyboard or pad navigation. It is a stand-in written from the game's calls, not NGUI's code; the game
// only looks it up, so it carries nothing.
using UnityEngine;

public class UIButtonKeys : MonoBehaviour
{
}
