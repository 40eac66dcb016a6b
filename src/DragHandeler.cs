/*
 * Drives a UI gear stick that the player drags from the current gear slot to the next.
 * gearHolder's children are the slots in order; gearNr counts from 1, so slot gearNr-1 is current
 * and slot gearNr is the target, and only the current slot's image shows. A drag starts a manual
 * shift on LevelManager and keeps the stick on a vertical or diagonal path. On release it either
 * snaps into the next slot and reports success, or springs back and reports failure.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragHandeler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler 
{
	Vector3 startPosition;
	Camera cam;
	public Transform gearHolder;
	Vector3 targetGearPosition;
	int gearNr = 1;

	void Awake(){
		cam = Singleton<LevelManager>.Instance.GetInputCamera();
		// Starts at 1, leaving only the first slot's image visible.
		for (int i = 1; i < gearHolder.childCount; i++) 
		{
			gearHolder.GetChild(i).GetComponent<Image>().enabled = false;
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		startPosition = gearHolder.GetChild(gearNr - 1).transform.position;
		// Lets raycasts pass through the stick while it is dragged; OnEndDrag turns blocking back
		// on.
		this.GetComponent<CanvasGroup>().blocksRaycasts = false;

		if (gearNr < gearHolder.childCount) 
		{
			targetGearPosition = gearHolder.GetChild (gearNr).transform.position;
		}
		Singleton<LevelManager>.Instance.StartManualShiftGear ();
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector3 fingerPosition = Input.mousePosition;
		this.transform.position = cam.ScreenToWorldPoint (fingerPosition);
		if (gearNr < gearHolder.childCount) 
		{
			// Odd gears move straight down: y stays between the target below and the start above,
			// with x and z fixed.
			if (gearNr % 2 == 1)
			{
				float yValue = 0;
				if (this.transform.position.y > startPosition.y)
				{
					yValue = startPosition.y;
				}else if (this.transform.position.y < targetGearPosition.y)
				{
					yValue = targetGearPosition.y;
				}else
				{
					yValue = this.transform.position.y;
				}

				this.transform.position = new Vector3 (startPosition.x, yValue , startPosition.z);
			} else 
			{
				float yValue = 0;
				if (this.transform.position.y < startPosition.y)
				{
					yValue = startPosition.y;
				}else if (this.transform.position.y > targetGearPosition.y)
				{
					yValue = targetGearPosition.y;
				}else
				{
					yValue = this.transform.position.y;
				}

				float xValue = 0;
				if (this.transform.position.x < startPosition.x)
				{
					xValue = startPosition.x;
				}else if (this.transform.position.x > targetGearPosition.x)
				{
					xValue = targetGearPosition.x;
				}else
				{
					xValue = this.transform.position.x;
				}

				// Even gears move on a 45-degree line: x and y are clamped between start and
				// target, then the larger offset is applied to both. For example, start (0,0),
				// target (1,1) and finger at (0.3,0.8) put the stick at (0.8,0.8).
				float diagonalStep = Mathf.Max (Mathf.Abs (xValue - startPosition.x), Mathf.Abs (yValue - startPosition.y));
				this.transform.position = new Vector3(startPosition.x + diagonalStep, startPosition.y + diagonalStep, startPosition.z);
			}
		}else
		{
			// In the last gear there is no target, so the stick stays at its slot.
			this.transform.position = startPosition;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		this.GetComponent<CanvasGroup>().blocksRaycasts = true;
		if (gearNr < gearHolder.childCount) 
		{
			float xOffset = this.transform.position.x - targetGearPosition.x;
			float yOffset = this.transform.position.y - targetGearPosition.y;
			// Being within one world unit of the target on both axes counts as reaching it.
			if (xOffset >= -1 && xOffset <= 1 && yOffset >= -1 && yOffset <= 1) 
			{
				this.transform.position = targetGearPosition;
				gearHolder.GetChild(gearNr - 1).GetComponent<Image>().enabled = false;
				gearHolder.GetChild(gearNr).GetComponent<Image>().enabled = true;
				gearNr++;
				Singleton<LevelManager>.Instance.ManualShiftGear (true);
			} else 
			{
				this.transform.position = startPosition;
				Singleton<LevelManager>.Instance.ManualShiftGear (false);
			}
		}
	}
}
