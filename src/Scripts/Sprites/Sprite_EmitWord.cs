/*
 * Shows a word sprite briefly: Begin activates and plays the object's tweeners, sets the Text
 * child's sprite, waits the given seconds, fades alpha to zero over 0.3 seconds, then destroys the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_EmitWord : MonoBehaviour
{
    public void Begin(string spriteName, float time)
    {
        UITools.ActiveAndPlayAllTweener(this.gameObject);

        this.transform.Find("Text").GetComponent<UISprite>().spriteName = spriteName;

        StartCoroutine(WaitForSecondsAndFadeOut(time));
    }

    IEnumerator<YieldInstruction> WaitForSecondsAndFadeOut(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        Alphator.Begin(this.gameObject, 1f, 0f, 0.3f, OnFinish);
    }

    void OnFinish()
    {
        GameObject.Destroy(this.gameObject);
    }
}
