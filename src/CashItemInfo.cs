/*
 * Serializable record describing one cash-out option; the three MODE_ constants are the string
 * values defined for cashMode.
 */
using System;
using UnityEngine;

/// <summary>
/// 兑换项目信息
/// </summary>
[Serializable]
public class CashItemInfo
{
    public static readonly string MODE_OPEN = "open";
    public static readonly string MODE_ORDER = "order";
    public static readonly string MODE_ORDEROPEN = "order_open";
    public int id;
    public string cashMode;
    public float money;
    public int coin;
    public int clockIndays;
    public int weigh;
    public bool isreal;
    public string cashDesc;
    public bool disabled;
}
