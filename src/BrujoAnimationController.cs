/*
 * Adds nothing to EnemyAnimationController; the base behavior is used unchanged.
 */
using UnityEngine;
using SmartLocalization;


public class BrujoAnimationController : EnemyAnimationController
{
	
	
}
