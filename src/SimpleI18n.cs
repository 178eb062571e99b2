/*
 * Unity component whose Start and Update hooks have empty bodies.
 */
using UnityEngine;
using SmartLocalization;
public class SimpleI18n : MonoBehaviour {
	void Start(){}
	void Update(){}
}
