/*
 * Declares three callback signatures: one takes pointer event data, two take a float.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public delegate void TouchEventHandler(PointerEventData eventData);
public delegate void ScaleEventHandler(float scaleData);
public delegate void RotateEventHandler(float rotData);
