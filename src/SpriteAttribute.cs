/*
 * Carries no data; its meaning comes from whatever code inspects it.
 */
using UnityEngine;

public class SpriteAttribute : PropertyAttribute { }
