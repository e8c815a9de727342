/*
 * Base class for level-screen panels. It places a panel under a root and plays its tween
 * animations. m_tweening and m_forward are shared with subclasses, which use them to ignore clicks
 * and refresh panels during a tween. When a reverse tween ends, the panel destroys itself.
 */
using UnityEngine;

public abstract class Sprite_LevelNode : MonoBehaviour
{
    /// <summary>
    /// True from BeginTweener until the first tweener finishes; it stays false if the object has no
    /// tweeners.
    /// </summary>
    protected bool m_tweening = false;
    protected bool m_forward = false;

    public abstract void SetData(DataNodeBase dataNode);
    public abstract DataNodeBase GetData();

    public void SetParent(Sprite_LevelNode root)
    {
        // Passing false keeps the local transform; the panel is then centered at the root's origin
        // and activated.
        transform.SetParent(root.transform, false);
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
    }
    
    public void BeginTweener(bool forward)
    {
        m_forward = forward;
        // Begin forward tween.
        UITweener[] tw_row = gameObject.GetComponents<UITweener>();
        // Only the first tweener gets the finish callback, so OnFinishTweening runs when that one
        // tweener ends.
        bool first = false;
        foreach (UITweener tw in tw_row)
        {
            if (!first)
            {
                tw.onFinished.Add(new EventDelegate(OnFinishTweening));
                first = true;
                m_tweening = true;
            }

            tw.Play(forward);
        }

        if(forward)
        {
            // The transition sound plays only when the panel opens.
            SoundPlayer.Play("02_Dungeon/TweenUI", 6);
        }
    }

    public void OnFinishTweening()
    {
        m_tweening = false;

        // After a reverse tween the panel is destroyed; after a forward tween it stays.
        if(!m_forward)
        {
            Destroy(gameObject);
        }
    }
}
