using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Video;

public class StreamVideo : MonoBehaviour
{
	public RawImage rawImage;
	public VideoPlayer videoPlayer;
	VideoClip vc;

	public void PlayVid(VideoClip vid)
	{
		videoPlayer.clip = vid;
		StartCoroutine(PlayVideo());
	}

	public void Play()
	{
		StartCoroutine(PlayVideo());
	}

	public void StopVid()
	{
		videoPlayer.Stop();
	}

	IEnumerator PlayVideo()
	{
		// Checks once a second until the clip is prepared, then shows and plays it.
		videoPlayer.Prepare();

		WaitForSeconds waitTime = new WaitForSeconds(1);
		while (!videoPlayer.isPrepared)
		{
			yield return waitTime;
		}

		rawImage.texture = videoPlayer.texture;
		videoPlayer.Play();
	}
}
