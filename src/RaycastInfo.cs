/*
 * Pairs a screen ray with the physics hit it produced.
 */
using UnityEngine;
public class RaycastInfo
{
   public RaycastHit hit;
   public Ray ray;
}
