// Stand-in for the video player plugin's MediaPlayerCtrl: nothing is decoded; a video "plays" for
// Length seconds of game time, then OnEnd is raised.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public delegate void VideoEnd();

	public event VideoEnd OnEnd;

	/// <summary>The video played when nothing was loaded.</summary>
	public string m_strFileName;
	/// <summary>Playing length in seconds.</summary>
	const float Length = 5f;

	string url;
	bool playing;
	float position;

	/// <summary>Starts playing by itself.</summary>
	void Start()
	{
		Play();
	}

	/// <summary>Remembers the video and rewinds; a video already playing goes on with the new one.</summary>
	public void Load(string strFileName)
	{
		url = strFileName;
		position = 0f;
		Debug.Log("MediaPlayerCtrl: loaded " + url);
	}

	/// <summary>Plays from where it is; a video that ended plays again from the start.</summary>
	public void Play()
	{
		if (playing)
			return;
		playing = true;
		Debug.Log("MediaPlayerCtrl: playing " + (url ?? m_strFileName) + " (" + Length + " s)");
	}

	void Update()
	{
		if (!playing)
			return;
		position += Time.deltaTime;
		if (position < Length)
			return;
		playing = false;
		position = 0f;
		Debug.Log("MediaPlayerCtrl: end of " + (url ?? m_strFileName));
		if (OnEnd != null)
			OnEnd();
	}
}
