/*
 * Serializable pair of a currency type and an amount held as a float.
 */
using System;
using UnityEngine;


[Serializable]
public class Money
{
    public TypeMoney Type;
    public float Number;

    public Money()
    {
    }
}
