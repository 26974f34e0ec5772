/*
 * Moves a progress slider and pointer with the distance covered. Sequence changes turn the updates
 * on at Beginning and off at Retire or Finish.
 */
using UnityEngine;

public class BowlingDistanceMeter : MonoBehaviour {
	
	public UISprite character;
	public UISlider slider;
	public Transform pointer;

	Vector3 pointerPosition;

	bool updatePointer;

	void Awake() {
		BowlingManager.Instance.onChangeSequence += OnChangeSequence;
		updatePointer = false;
	}

	void Start() {
		pointerPosition = new Vector3(pointer.localPosition.x, 129.0f, pointer.localPosition.z);
	}

	void Update() {
		if (!updatePointer) {
			return;
		}

		// This gives the share of the field covered, from 0 at the start to 1 at full length.
		float rate = BowlingManager.Instance.level.mileage / BowlingManager.Instance.level.fieldLength;

		slider.value = rate;
		
		// This works out to 129 + 274 × rate: 0 gives 129, 0.5 gives 266 and 1 gives 403.
		pointerPosition.y = 129.0f - -274.0f * rate;
		pointer.localPosition = pointerPosition;
	}

	void OnChangeSequence(BowlingSequence sequence) {
		switch (sequence) {
			case BowlingSequence.Beginning:
				updatePointer = true;
				break;
			case BowlingSequence.Retire:
			case BowlingSequence.Finish:
				updatePointer = false;
				break;
		}
	}
}
