/*
 * One line of an order made of a name, an amount and a unit price. Both property setters keep
 * totalPrice equal to amount times price. It converts to and from lists of strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class OrderRow
{
    public string name;

    int m_amount;

    public int Amount
    {
        get
        {
            return m_amount;
        }
        set
        {
            m_amount = value;
            totalPrice = m_amount * m_sinlePrice;
        }
    }

    float m_sinlePrice;

    public float SinglePrice
    {
        get
        {
            return m_sinlePrice;
        }
        set
        {
            m_sinlePrice = value;
            totalPrice = m_amount * m_sinlePrice;
        }
    }

    /// <summary>
    /// Recomputed by both setters, so Amount 3 with SinglePrice 2.5 gives 7.5.
    /// </summary>
    public float totalPrice;

    public OrderRow()
    {
        name = "";
        Amount = 0;
        SinglePrice = 0f;
    }

    public OrderRow(string _name)
    {
        name = _name;
        Amount = 0;
        SinglePrice = 0f;
    }

    public OrderRow(string _name, int _amount)
    {
        name = _name;
        Amount = _amount;
        SinglePrice = 0f;
    }

    public OrderRow(string _name, int _amount, float _singlePrice)
    {
        name = _name;
        Amount = _amount;
        SinglePrice = _singlePrice;
    }

    /// <summary>
    /// Fills the name, amount and price in that order. Missing entries keep their current values.
    /// int.Parse and float.Parse throw on text that is not a number and read it with the current
    /// culture.
    /// </summary>
    public void ParseList(List<string> list)
    {
        if (list.Count > 0)
            name = list[0];

        if (list.Count > 1)
            Amount = int.Parse(list[1]);

        if (list.Count > 2)
            SinglePrice = float.Parse(list[2]);
    }

    public List<string> ToList()
    {
        List<string> list = new List<string>();

        list.Add(name);
        list.Add(Amount.ToString());
        list.Add(SinglePrice.ToString());
        // The total is written as a fourth entry, which ParseList does not read back.
        list.Add(totalPrice.ToString());

        return list;
    }
}
