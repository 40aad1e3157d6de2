/*
 * On click, sets target active or inactive by state; does nothing without a target.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick () {
		if (target != null) NGUITools.SetActive(target, state);
	}
}
