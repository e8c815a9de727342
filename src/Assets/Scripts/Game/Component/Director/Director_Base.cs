/*
 * Runs a scripted tutorial as a queue of steps played one at a time on a mask overlay. Subclasses
 * enqueue steps in Start through the Add helpers and then call base.Start, which dispatches the
 * first step and then calls OnCompleted. NextInstruction dequeues a step and hands it to the
 * MaskToolMain instance, a coroutine, a simulated click or a custom delegate, passing itself as
 * the finish callback so each step starts the next one. Hole steps find UI objects under "UI Root"
 * by path and turn their combined bounds into one rectangle in this object's local space. When the
 * queue is empty, the director destroys its own game object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Director_Base : MonoBehaviour
{
	/// <summary>
	/// Custom steps receive the callback that runs the next step; the sequence advances only when
	/// the delegate invokes onFinish.
	/// </summary>
	protected delegate void CustomAction (VoidDelegate onFinish);
	protected delegate void CustomActionWithParam (VoidDelegate onFinish, object param);

	MaskToolMain	m_maskTool;
	/// <summary>
	/// Pending steps in play order. The queue is filled before base.Start and drained by
	/// NextInstruction, one step per finish callback.
	/// </summary>
	protected Queue<Instruction> m_instruction = new Queue<Instruction>();
	/// <summary>
	/// Set in Awake from the object named "UI Root". Every selection path in this class and its
	/// subclasses is resolved relative to it.
	/// </summary>
	protected Transform m_uiRoot;


    /// <summary>
    /// Sends NGUI's OnClick message to the object at the given path, and does nothing if the path
    /// is not found.
    /// </summary>
    protected void ClickObject(string selection)
    {
        Transform theObject = m_uiRoot.Find(selection);
        if (theObject != null){

            UICamera.Notify(theObject.gameObject, "OnClick", null);
        }
    }
    GameObject GetGameObject(string selection)
    {
        Transform theObject = m_uiRoot.Find(
                            selection);
        return theObject == null ? null : theObject.gameObject;
    }
    /// <summary>
    /// Returns the child at index of the found object, or null when the path is missing or index is
    /// not below childCount. For example, a Table with 3 children and index 0 gives its first
    /// child.
    /// </summary>
    GameObject GetGameObject(string selection, int index)
    {
        Transform theObject = m_uiRoot.Find(
                            selection);
        return theObject == null || theObject.childCount <= index ? null :
                            theObject.GetChild(index).gameObject;
    }

	protected virtual void Awake()
	{
		// The mask tool is created under this director's transform, which is also the space
		// ProcessMaskToolByGamgeObjects measures hole positions in.
		m_maskTool = MaskToolMain.Initialize(transform);
		m_uiRoot = GameObject.Find("UI Root").transform;
	}


	protected virtual void Start()
	{
		// BeginTutorial only dispatches the first step, and later steps run from callbacks. As a
		// result, OnCompleted is called right after that first step starts, not once the queue has
		// drained.
		BeginTutorial();
		OnCompleted();

	}

	protected virtual void OnDestroy()
	{
		if (!MainGameRoot.s_quiting && m_instruction.Count == 0){
			
		}
	}

	/// <summary>
	/// Hole at a fixed position and size in mask space. It leaves m_selections null, which makes
	/// NextInstruction use m_position instead of looking objects up.
	/// </summary>
	protected virtual void AddHoleInstruction(Vector3 position, int width, int height, string text, MaskToolMain.TextPosition textPos)
	{
		m_instruction.Enqueue(new HoleInstruction(){
            m_position = position,
            m_width = width,
            m_height = height,
            m_waiting = false,
            m_text = text,
            m_textPos = textPos
			});
	}
	/// <summary>
	/// extended is the padding added to both the width and the height of the measured bounds. A
	/// childIndex of -1 means the object at the path itself is highlighted.
	/// </summary>
	protected virtual void AddHoleInstruction(string objectName, int extended, bool waiting, string text, MaskToolMain.TextPosition textPos)
	{
		m_instruction.Enqueue(new HoleInstruction(){
            m_selections = new List<string>(){objectName},
            m_childIndex = -1,
            m_width = extended,
            m_height = extended,
            m_waiting = waiting,
            m_text = text,
            m_textPos = textPos,
			});
	}
	protected virtual void AddHoleInstruction(string objectName, string ignore, int extended, bool waiting, string text, MaskToolMain.TextPosition textPos)
	{
		m_instruction.Enqueue(new HoleInstruction(){
            m_selections = new List<string>(){objectName},
            m_childIndex = -1,
            m_ignore = ignore,
            m_width = extended,
            m_height = extended,
            m_waiting = waiting,
            m_text = text,
            m_textPos = textPos,
			});
	}
	/// <summary>
	/// childIndex selects a child of the found object by position; for example, 0 highlights the
	/// first row of a table.
	/// </summary>
	protected virtual void AddHoleInstruction(string objectName, int childIndex, int extended, bool waiting, string text, MaskToolMain.TextPosition textPos)
	{
		m_instruction.Enqueue(new HoleInstruction(){
            m_selections = new List<string>(){objectName},
            m_childIndex = childIndex,
            m_width = extended,
            m_height = extended,
            m_waiting = waiting,
            m_text = text,
            m_textPos = textPos,
			});
	}
	/// <summary>
	/// childName is looked up under the chosen child; if it is not found there, the child itself is
	/// highlighted.
	/// </summary>
	protected virtual void AddHoleInstruction(string objectName, int childIndex, string childName, int extended, bool waiting, string text, MaskToolMain.TextPosition textPos)
	{
		m_instruction.Enqueue(new HoleInstruction(){
            m_selections = new List<string>(){objectName},
            m_childIndex = childIndex,
            m_childName = childName,
            m_width = extended,
            m_height = extended,
            m_waiting = waiting,
            m_text = text,
            m_textPos = textPos,
			});
	}
	/// <summary>
	/// Names are joined by plain concatenation, so mainName must end with the separator, as in
	/// "…/Stage(Clone)/" + "T1S0". One hole covers all the objects that are found.
	/// </summary>
	protected virtual void AddHoleInstruction(string mainName, string subName01, string subName02, int extended, bool waiting, string text, MaskToolMain.TextPosition textPos)
	{
		List<string> names = new List<string>(){
            mainName + subName01,
            mainName + subName02
			};
		m_instruction.Enqueue(new HoleInstruction(){
            m_selections = names,
            m_childIndex = -1,
            m_width = extended,
            m_height = extended,
            m_waiting = waiting,
            m_text = text,
            m_textPos = textPos,
			});
	}
	protected virtual void AddHoleInstruction(string mainName, string subName01, string subName02, string subName03, int extended, bool waiting, string text, MaskToolMain.TextPosition textPos)
	{
		List<string> names = new List<string>(){
            mainName + subName01,
            mainName + subName02,
            mainName + subName03,
			};
		m_instruction.Enqueue(new HoleInstruction(){
            m_selections = names,
            m_childIndex = -1,
            m_width = extended,
            m_height = extended,
            m_waiting = waiting,
            m_text = text,
            m_textPos = textPos,
			});
	}
	protected virtual void AddHoleInstruction(List<string> objectNames, int extended, bool waiting, string text, MaskToolMain.TextPosition textPos)
	{
		m_instruction.Enqueue(new HoleInstruction(){
            m_selections = objectNames,
            m_childIndex = -1,
            m_width = extended,
            m_height = extended,
            m_waiting = waiting,
            m_text = text,
            m_textPos = textPos,
			});
	}
	protected virtual void AddConversationInstruction(string portrait, string text)
	{
		m_instruction.Enqueue(new ConversationInstruction(){m_portrait = portrait, m_text = text});
	}
	protected virtual void AddWaitingInstruction()
	{
		m_instruction.Enqueue(new WaitingInstruction());
	}
	protected virtual void AddClickInstruction(string selection)
	{
		m_instruction.Enqueue(new ClickInstruction(){m_selection = selection});
	}
	/// <summary>
	/// block is passed to SetupHiding for the duration of the timer; it defaults to false.
	/// </summary>
	protected virtual void AddWaitForSecondsInstruction(float seconds, bool block = false)
	{
		m_instruction.Enqueue(new WaitForSecondsInstruction(){m_seconds = seconds, m_block = block});
	}
	protected virtual void AddCustomInstruction(CustomAction customAction)
	{
		m_instruction.Enqueue(new CustomInstruction(){m_customAction = customAction});
	}
	protected virtual void AddCustomInstruction(CustomActionWithParam customAction, object param = null)
	{
		m_instruction.Enqueue(new CustomInstructionWithParam(){m_customAction = customAction, m_param = param});
	}
	protected virtual void BeginTutorial()
	{
		NextInstruction();
	}
	/// <summary>
	/// Each branch passes NextInstruction as the finish callback, so the queue advances only when
	/// the current step reports it is done. A click step advances at once, within the same call.
	/// </summary>
	void NextInstruction()
	{
		if (m_instruction.Count > 0){
			Instruction currentIns = m_instruction.Dequeue();
			if(currentIns is HoleInstruction){
				HoleInstruction holeIns = (HoleInstruction)currentIns;
                // Objects that cannot be found are skipped, so a hole may cover only some of the
                // selections. If none is found, the list is empty and
                // ProcessMaskToolByGamgeObjects falls back to a 32 by 32 hole.
                if (holeIns.m_selections != null && holeIns.m_selections.Count > 0){
                    List<GameObject> targetGameObjects = new List<GameObject>();
                    foreach (var item in holeIns.m_selections) {
                        // A negative m_childIndex means the object at the path is used directly,
                        // not one of its children.
                        var targetGameObj = holeIns.m_childIndex < 0 ?
                            GetGameObject(item) : GetGameObject(item, holeIns.m_childIndex);

                        if (targetGameObj != null) {
                            if (holeIns.m_childName != null) {
                                var subTransform = targetGameObj.transform.Find(holeIns.m_childName);
                                targetGameObj = subTransform != null ? subTransform.gameObject : targetGameObj;
                            }

                            targetGameObjects.Add(targetGameObj);
                        }
                    }

                    ProcessMaskToolByGamgeObjects(targetGameObjects,
                        holeIns.m_waiting, holeIns.m_width, holeIns.m_height, holeIns.m_text, holeIns.m_textPos, NextInstruction);

                } else {
                    // With no selections, the stored m_position, m_width and m_height are used as
                    // they are, without any measuring.
                    if (holeIns.m_waiting){
						m_maskTool.SetupHoleWaiting(holeIns.m_position, holeIns.m_width, holeIns.m_height, 
							holeIns.m_text, holeIns.m_textPos,NextInstruction);
					}else{
						m_maskTool.SetupHole(holeIns.m_position, holeIns.m_width, holeIns.m_height, 
							holeIns.m_text, holeIns.m_textPos,NextInstruction);
					}
                }

			}else if(currentIns is ConversationInstruction){
				ConversationInstruction convIns = (ConversationInstruction)currentIns;
				m_maskTool.SetupConversation(convIns.m_portrait, convIns.m_text, NextInstruction);

			}else if(currentIns is WaitingInstruction){
				m_maskTool.SetupWaiting(NextInstruction);

			}else if(currentIns is ClickInstruction){
				ClickInstruction clickIns = (ClickInstruction)currentIns;
                var go = GetGameObject(clickIns.m_selection);
                if (go != null) {
				    UICamera.Notify(go, "OnClick", null);
                }
				NextInstruction();

			}else if(currentIns is WaitForSecondsInstruction){
				WaitForSecondsInstruction waitIns = (WaitForSecondsInstruction)currentIns;
				// The overlay is switched to its hiding state, with m_block passed on, before the
				// coroutine waits and then advances.
				m_maskTool.SetupHiding(waitIns.m_block);
				StartCoroutine(WaitSecondsAndDo(waitIns.m_seconds, NextInstruction));
				
			}else if(currentIns is CustomInstruction){
				CustomInstruction customIns = (CustomInstruction)currentIns;
				customIns.m_customAction(NextInstruction);
				
			}else if(currentIns is CustomInstructionWithParam){
				CustomInstructionWithParam customIns = (CustomInstructionWithParam)currentIns;
				customIns.m_customAction(NextInstruction, customIns.m_param);
				
			}
		}else{
			// Destroying the director ends the sequence, and any coroutines running on this object
			// stop with it.
			Destroy(gameObject);
		}
	}

	protected void ClearMaskTool(){
		m_maskTool.SetupEmpty();
	}

	protected void ProcessMaskToolByGamgeObjects(GameObject go, bool waiting, int origWidth, int origHeight, string text, MaskToolMain.TextPosition textPos, VoidDelegate onFinish)
	{
		ProcessMaskToolByGamgeObjects(new List<GameObject>{go}, waiting, origWidth, origHeight, text, textPos, onFinish);
	}

	/// <summary>
	/// Measures the union of the widgets' rectangles in this director's local space and opens one
	/// hole around it, padded by origWidth and origHeight. For one widget 100 wide and 40 high at
	/// scale 1, with a BottomLeft pivot at (10, 20), the bounds run from (10, 20) to (110, 60).
	/// With a padding of 2, the hole is 102 by 42, centred at (60, 40).
	/// </summary>
	protected void ProcessMaskToolByGamgeObjects(List<GameObject> goList, bool waiting, int origWidth, int origHeight, string text, MaskToolMain.TextPosition textPos, VoidDelegate onFinish)
	{
		// Bounds start inverted so that the first widget sets them. With an empty list they stay
		// inverted, and the check below picks the fallback.
		float minX	= float.MaxValue;
		float minY	= float.MaxValue;
		float maxX	= float.MinValue;
		float maxY	= float.MinValue;
		Vector3	position = Vector3.zero;
		int	width = 0;
		int	height = 0;
        foreach (var item in goList) {
            

		    UIWidget uiWidget = item.GetComponent<UIWidget>();
		    // The temporary object is first placed at the widget's pivot with zero local offset,
		    // then reparented here while keeping its world transform. Its local position and scale
		    // then give the pivot and the accumulated scale in this director's space.
		    GameObject dupe = new GameObject("Dupe");
		    dupe.transform.SetParent(item.transform, false);
		    dupe.transform.SetParent(transform, true);
		    Vector3	localPos = dupe.transform.localPosition;
		    // Moves from the pivot to the widget's centre vertically: bottom pivots shift up by
		    // half the scaled height and top pivots shift down; middle-row pivots need no shift.
		    float extended = uiWidget.height * dupe.transform.localScale.y * 0.5f;
		    switch(uiWidget.pivot){
		    case UIWidget.Pivot.BottomLeft:
		    case UIWidget.Pivot.Bottom:
		    case UIWidget.Pivot.BottomRight:
			    localPos += new Vector3(0f, extended, 0f);
			    break;
		    case UIWidget.Pivot.TopLeft:
		    case UIWidget.Pivot.Top:
		    case UIWidget.Pivot.TopRight:
			    localPos -= new Vector3(0, extended, 0f);
			    break;
		    }
		    // Same correction horizontally: left pivots shift right by half the scaled width and
		    // right pivots shift left.
		    extended = uiWidget.width * dupe.transform.localScale.x * 0.5f;
		    switch(uiWidget.pivot){
		    case UIWidget.Pivot.TopLeft:
		    case UIWidget.Pivot.Left:
		    case UIWidget.Pivot.BottomLeft:
			    localPos += new Vector3(extended, 0f, 0f);
			    break;
		    case UIWidget.Pivot.TopRight:
		    case UIWidget.Pivot.Right:
		    case UIWidget.Pivot.BottomRight:
			    localPos -= new Vector3(extended, 0f, 0f);
			    break;
		    }
            float gameObjWidth = dupe.transform.localScale.x  * uiWidget.width;
            float gameObjHeight = dupe.transform.localScale.y * uiWidget.height;
            minX = Utils.Min(minX, localPos.x - gameObjWidth*0.5f);
		    minY = Utils.Min(minY, localPos.y - gameObjHeight*0.5f);
		    maxX = Utils.Max(maxX, localPos.x + gameObjWidth*0.5f);
		    maxY = Utils.Max(maxY, localPos.y + gameObjHeight*0.5f);
		    // Unity defers Destroy to the end of the frame, so the temporary objects remain until
		    // then.
		    Destroy(dupe);
        }
		if(maxX > minX && maxY > minY){
			position = new Vector3((minX + maxX)*0.5f, (minY + maxY)*0.5f, 0f);
			// The span is rounded to whole units before the padding is added.
			width = Utils.RoundToInt(maxX - minX) + origWidth;
			height = Utils.RoundToInt(maxY - minY) + origHeight;
		}else{
            // The fallback hole is centred at the origin, since position stays at Vector3.zero.
            width = 32;
            height = 32;
			Debug.Log("Cannot find the game object!!");
		}
		if (waiting){
			m_maskTool.SetupHoleWaiting(position, width, height, 
				text, textPos, onFinish);
		}else{
			m_maskTool.SetupHole(position, width, height, 
				text, textPos, onFinish);
		}
	}

	protected IEnumerator WaitSecondsAndDo(float time, VoidDelegate something)
	{
		yield return new WaitForSeconds(time);
		something();
	}

	protected abstract void OnCompleted();

	/// <summary>
	/// Step kinds; NextInstruction tells them apart with type checks.
	/// </summary>
	protected abstract class Instruction{}
	protected class HoleInstruction:Instruction
	{
		public List<string>		m_selections;
		/// <summary>
		/// A value of -1 means no child lookup. m_width and m_height are padding when selections
		/// exist, and the full hole size when only m_position is used.
		/// </summary>
		public int				m_childIndex = -1;
		public string			m_childName;
		public string			m_ignore;
		public Vector3			m_position;
		public int				m_width;
		public int				m_height;
		public bool				m_waiting;
		public string			m_text;
		public MaskToolMain.TextPosition		m_textPos;
	}
	protected class ConversationInstruction:Instruction
	{
		public string			m_portrait;
		public string			m_text;
	}
	protected class WaitingInstruction:Instruction
	{
		
	}
	protected class ClickInstruction:Instruction
	{
		public string			m_selection;
	}
	protected class WaitForSecondsInstruction:Instruction
	{
		public float			m_seconds;
		/// <summary>
		/// Passed to SetupHiding while the wait runs.
		/// </summary>
		public bool				m_block;
	}
	
	protected class CustomInstruction:Instruction
	{
		public CustomAction	m_customAction;
	}
	protected class CustomInstructionWithParam:Instruction
	{
		public CustomActionWithParam	m_customAction;
		public object					m_param;
	}
}
