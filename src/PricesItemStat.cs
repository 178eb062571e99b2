/*
 * Serializable root of the prices document, holding one object per price category plus an
 * enemyThrowDamageHard value that starts at 2.
 */
using System;
using UnityEngine;

[Serializable]
public class PricesItemStat
{
	public string message = string.Empty;
	public CoinsItemStat coins;
	public Potions potions;
	public Arrows arrows;
	public Bracers bracers;
	public EnemyHealth enemy_health;
	public RechargeStamina recharge_stamina;
	public RechargeStaminaMedium recharge_stamina_medium;
	public RechargeStaminaHard recharge_stamina_hard;
	public DropPercentaje drop_percentage;
	public int enemyThrowDamageHard = 2;
}
