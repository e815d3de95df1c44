/*
 * Moves a knife that follows one pointer or touch, lets it lock onto a tofu piece and drag along
 * that piece's two-point knife path, and ejects the smaller group of pieces once the cut is
 * finished. Update runs UpdateLogic first, which still uses the previous frame's activeInputId,
 * and only then picks this frame's controlling input and sets the knife's visibility. UpdateLogic
 * tracks cut progress and state changes on the held TofuTouchScript, springs the knife between
 * pointer and path positions, and fades the cut sound. FinishCut does the ejection and reuses
 * three lists across cuts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class MoveKnife : MonoBehaviour
{

	public Transform mousePivot;

	public Animator knifeAnim;

	public GameObject currentCutGroup;

	/// <summary>
	/// ~0 selects every layer; an input only controls the knife while its position overlaps a
	/// collider on these layers.
	/// </summary>
	public LayerMask activatorLayers = ~0;

	public LayerMask tofuLayers = ~0;

	/// <summary>
	/// Held across frames only while its state is Cutting; otherwise it is cleared at the end of
	/// the pressed branch.
	/// </summary>
	TofuTouchScript cuttingObject;

	public Vector2 mouseOffset;

	/// <summary>
	/// Progress is measured along the knife path, with 0 at knifePath[0] and 1 at knifePath[1], so
	/// 0.85 finishes the cut at 85% of the path.
	/// </summary>
	public float stopCutTolerance = 0.85f;

	public SoundDefinition startCutting;

	public SoundDefinition finishCutSound;

	public SoundSource cutSound;

	enum PositionType
	{
		Mouse,
		Cutting
	}

	PositionType currentPosType;

	/// <summary>
	/// Holds the knife's x offset from its target, which decays toward zero; the y spring below
	/// does the same for y.
	/// </summary>
	ImplicitSpringBodyState positionTypeSpringX;



	ImplicitSpringBodyState positionTypeSpringY;



	int activeInputId;

	Vector2 inputPosition;

	bool show;
    void Update()
	{
		if (!GameState.instance.isPaused)
			UpdateLogic();
		InputHandle activeHandle = TouchInputManager.instance.GetInputHandleByFingerId(activeInputId);
		// Keep the current finger only while it stays over an activator; otherwise take the first
		// handle by raw index that is over one.
		if (activeHandle && !Physics2D.OverlapPoint(activeHandle.position, activatorLayers))
			activeHandle = null;
		if (!activeHandle)
		{
			for (int i = 0; i < TouchInputManager.instance.inputHandleCount; ++i)
			{
				var handle = TouchInputManager.instance.GetInputHandleByRawId(i);
				if (Physics2D.OverlapPoint(handle.position, activatorLayers))
				{
					activeHandle = handle;
					break;
				}
			}
		}
		// -2 marks that no input controls the knife.
		activeInputId = activeHandle ? activeHandle.inputId : -2;
		show = activeHandle != null && !GameState.instance.isPaused
			&& !StepState.instance.success;
		knifeAnim.SetBool("isVisible", show);
	}
    void UpdateLogic()
	{
		InputHandle activeHandle = TouchInputManager.instance.GetInputHandleByFingerId(activeInputId);
		float cutTime = 0;//how far along we are in the current cut (on the current knife path)
		float cutSpeed = 0;//how fast the cut is moving along
		if (activeHandle)
		{
			var lastInputPosition = inputPosition;//track how we've moved
			inputPosition = activeHandle.position;
			// Only the tofu search uses this offset point; cut progress is measured from the raw
			// inputPosition.
			Vector2 positionOffset = inputPosition + mouseOffset + new Vector2(-0.2f, -0.2f);
			DebugExtension.DebugPoint(positionOffset, Color.magenta, 1, 0, true);
			if (activeHandle.IsPointerPressed)
			{
				//attempt to get an object if we don't have one

				if (!cuttingObject)
				{
					var hitSearch = Physics2D.OverlapPoint(positionOffset, tofuLayers);
					if (hitSearch != null)
					{
						cuttingObject = hitSearch.transform.GetComponent<TofuTouchScript>();
						if (!cuttingObject || cuttingObject.state != TofuTouchScript.State.ReadyForCutting)
							cuttingObject = null;//not ready to cut
					}
				}

				if (cuttingObject)
				{
					var start = cuttingObject.knifePath[0].position;
					var end = cuttingObject.knifePath[1].position;
					// Used later as the LerpUnclamped parameter between the two path points, so it
					// can fall below 0 or above 1.
					cutTime = MathUtils.NearestPointOnLine(start, end, inputPosition);
					// A zero deltaTime would divide by zero, so cutSpeed stays 0 in that frame.
					if (Time.deltaTime > 0)
					{
						cutSpeed = (cutTime - MathUtils.NearestPointOnLine(start, end, lastInputPosition)) / Time.deltaTime;
					}

					var newState = cuttingObject.state;
					switch (cuttingObject.state)
					{
						case TofuTouchScript.State.ReadyForCutting:
							//wait 'till we're over the path
							var padSpeed = Mathf.Max(0, cutSpeed) * 0.02f;
							var padMax = 0.4f;
							var pad = Mathf.Min(padSpeed,padMax);
							if (cuttingObject.knifePath.Count > 0 && cutTime < cuttingObject.cutProgress + cuttingObject.startCutPadding + pad && cutTime >= -cuttingObject.startCutPadding
							&& cutSpeed > 0)
							{
								//start cutting
								newState = TofuTouchScript.State.Cutting;
								AudioSystem.Play(startCutting, gameObject);
							}
							break;
						case TofuTouchScript.State.Cutting:
							// Progress never moves backwards, so pulling back does not undo
							// cutting already done.
							var newProgress = Mathf.Max(cutTime, cuttingObject.cutProgress);
							cuttingObject.cutProgress = newProgress;
							if (cuttingObject.cutProgress > stopCutTolerance)
							{
								//finished cutting
								newState = TofuTouchScript.State.FinishedCutting;
							}
							else if (cutTime < -cuttingObject.startCutPadding)
							{
								//no longer cutting
								newState = TofuTouchScript.State.ReadyForCutting;
							}
							break;
					}
					if (newState != cuttingObject.state)
					{
						cuttingObject.state = newState;
						if (cuttingObject.state == TofuTouchScript.State.FinishedCutting)
						{
							FinishCut();
						}
					}
				}

				// The held piece is dropped once it is ready again or finished.
				if (cuttingObject && cuttingObject.state != TofuTouchScript.State.Cutting)
					cuttingObject = null;//clear cutting object on release or finished cut
			}
			else if (cuttingObject)
			{
				//release cutting on mouse up
				cuttingObject.state = TofuTouchScript.State.ReadyForCutting;
				cuttingObject = null;
			}
		}
		else if (cuttingObject)
		{
			//release cutting when no input controls the knife
			cuttingObject.state = TofuTouchScript.State.ReadyForCutting;
			cuttingObject = null;
		}
		//move the knife to where it needs to be on cutting paths
		Vector3 targetPosition;
		PositionType targetPosType;
		if (cuttingObject && cuttingObject.state == TofuTouchScript.State.Cutting)
		{
			targetPosType = PositionType.Cutting;
			targetPosition = Vector3.LerpUnclamped(cuttingObject.knifePath[0].position, cuttingObject.knifePath[1].position, cutTime);
		}
		else //default behavior, at mouse pos
		{
			targetPosType = PositionType.Mouse;
			targetPosition = (Vector3)inputPosition + (Vector3)mouseOffset - mousePivot.transform.localPosition + Vector3.forward * -5;
		}
		// On a mode switch the spring starts at the knife's current offset from the new target, so
		// the knife eases over instead of jumping.
		if (targetPosType != currentPosType)
		{
			currentPosType = targetPosType;
			var offset = transform.position - targetPosition;
			positionTypeSpringX.x = offset.x;
			positionTypeSpringY.x = offset.y;
		}
		var springFrequency = 100f;
		positionTypeSpringX = ImplicitSpring.simple_spring_damper_implicit(positionTypeSpringX.x, positionTypeSpringX.v, (0), springFrequency, Time.deltaTime);
		positionTypeSpringY = ImplicitSpring.simple_spring_damper_implicit(positionTypeSpringY.x, positionTypeSpringY.v, (0), springFrequency, Time.deltaTime);

		transform.position = new Vector3(targetPosition.x + positionTypeSpringX.x, targetPosition.y + positionTypeSpringY.x, targetPosition.z);

		//update the sound
		var maxCutSpeed = 6;
		// Example: cutSpeed 3 gives volume 0.5, 6 or more gives 1, and backwards motion gives 0;
		// pitch aims at the same value.
		var targetVolume = cuttingObject && cuttingObject.state == TofuTouchScript.State.Cutting ? Mathf.Clamp01((cutSpeed) / maxCutSpeed) : 0;
		// At 60 fps the factor is 0.25, so each frame closes about a quarter of the gap.
		cutSound.instance.normalizedVolume = Mathf.Lerp(cutSound.instance.normalizedVolume, targetVolume, Time.deltaTime * 15f);
		cutSound.instance.normalizedPitch = Mathf.Lerp(cutSound.instance.normalizedPitch, targetVolume, Time.deltaTime * 15f);
	}
	List<TofuTouchScript> allTofus = new List<TofuTouchScript>();
	List<TofuTouchScript> leftElements = new List<TofuTouchScript>();
	List<TofuTouchScript> rightElements = new List<TofuTouchScript>();
	void FinishCut()
	{
        cuttingObject.cutProgress = 1;
        AudioSystem.Play(finishCutSound, gameObject);

        //finish cutting task
        FindObjectOfType<TaskMessageSequence>().FinishTask(0);
        //eject pieces
        currentCutGroup.GetComponentsInChildren<TofuTouchScript>(allTofus);
        // Already ejected pieces are removed, iterating backwards so RemoveAt does not skip
        // entries.
        for (int i = allTofus.Count-1;i>=0;i--)
		{
			if (allTofus[i].state == TofuTouchScript.State.Ejected)
				allTofus.RemoveAt(i);
		}
		// The left group holds the cut piece and everything before it; the smaller group is
		// ejected, and ties go to the left. Example: with 5 pieces and index 1, left has 2 and
		// right has 3, so pieces 0 and 1 fly.
		var selectedPieceIndex = allTofus.IndexOf(cuttingObject);
		leftElements.Clear();
		rightElements.Clear();
		for(int i = 0;i < allTofus.Count;i++)
		{
			if (i <= selectedPieceIndex)
				leftElements.Add(allTofus[i]);
			if (i > selectedPieceIndex)
				rightElements.Add(allTofus[i]);
		}
		var selectedElements = leftElements.Count <= rightElements.Count ? leftElements: rightElements;
		//in the event that both are captured, eject everything instead (just in case)
		if (selectedElements.Count == allTofus.Count - 1)
			selectedElements = allTofus;
		for (int i = 0;i < selectedElements.Count;i++)
		{
			var ele = selectedElements[i];
			ele.state = TofuTouchScript.State.Ejected;
			var rb = ele.GetComponent<Rigidbody2D>();
			rb.gravityScale = 9.18f;
			// Subtracting 0.01 gives a piece at the same x, including the cut piece itself, a sign
			// of -1 instead of Mathf.Sign(0)'s 1.
			float signZ = Mathf.Sign(ele.transform.position.x - cuttingObject.transform.position.x - 0.01f);
			Vector2 force = new Vector2(1200f, -3) * signZ;
			rb.AddForce(force);
			// A disabled collider no longer takes part in collisions or Physics2D.OverlapPoint
			// searches.
			ele.GetComponent<PolygonCollider2D>().enabled = false;
		}
    }
}
