/*
 * Holds three effect objects and a buff list, with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComBuffs : MonoBehaviour
{
  public GameObject magentaEffect, cyanEffect, yellowEffect;
  public List<DataBuff> allBuffs = new List<DataBuff>();
}
