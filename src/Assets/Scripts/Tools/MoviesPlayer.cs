/*
 * On start, plays the movie at the given path full screen on black, with controls hidden and
 * scaled to fill. It logs the play call's result and, two frame ends later, a completion line.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UI2DSprite))]
public class MoviesPlayer : MonoBehaviour {
    // Use this for initialization
    void Start() {
        StartCoroutine(PlayStreamingVideo("Movies/VideoInitHD.mp4"));
    }

    IEnumerator PlayStreamingVideo(string url) {
        bool res = Handheld.PlayFullScreenMovie(
            url, Color.black, FullScreenMovieControlMode.Hidden,
            FullScreenMovieScalingMode.AspectFill);
        Debug.Log(res);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Debug.Log("Video playback completed.");
    }

    // Update is called once per frame
    void Update() {

    }
}
