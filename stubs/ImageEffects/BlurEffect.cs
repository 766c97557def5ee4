// Stand-in for the BlurEffect image effect (Unity standard assets): a plain behaviour that is switched on and off; no blur is drawn.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}
