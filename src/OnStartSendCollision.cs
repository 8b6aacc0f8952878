/*
 * Finds the nearest EffectSettings by searching upward through ancestors, then sends it an empty
 * CollisionInfo once Start runs and again on each later enable.
 */
using UnityEngine;

public class OnStartSendCollision : MonoBehaviour
{
    private EffectSettings effectSettings;
    private bool isInitialized;
    
    private void GetEffectSettingsComponent(Transform tr)
    {
        Transform parent = tr.parent;
        // GetComponentInChildren also checks the parent itself, so the search climbs one level per
        // call and stops at the scene root.
        if (parent!=null)
        {
            effectSettings = parent.GetComponentInChildren<EffectSettings>();
            if (effectSettings==null)
            {
                GetEffectSettingsComponent(parent.transform);
            }
        }
    }

    private void Start()
    {
        GetEffectSettingsComponent(transform);
        effectSettings.OnCollisionHandler(new CollisionInfo());
        isInitialized = true;
    }

    private void OnEnable()
    {
        // Start runs after the first OnEnable, so this flag keeps that first enable from sending
        // before the search has run.
        if (isInitialized)
        {
            effectSettings.OnCollisionHandler(new CollisionInfo());
        }
    }
}
