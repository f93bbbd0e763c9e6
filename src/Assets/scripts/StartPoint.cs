/*
 * Publishes the instance that awoke most recently through the static self field.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour {

	static public StartPoint self;
	
	void Awake () {
		self = this;
	}
}
