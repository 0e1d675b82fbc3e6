// Stand-in for the video player plugin's VideoTexture: the component that shows the video; nothing
// is drawn, so it holds nothing.
using UnityEngine;

public class VideoTexture : MonoBehaviour
{
}
