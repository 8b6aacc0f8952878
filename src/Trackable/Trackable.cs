/*
 * Declares a callback signature that receives a newly created Vuforia image target behaviour.
 */
namespace Trackable
{
    using UnityEngine;
    using Vuforia;

    public delegate void NewTargetCreatedHandler(ImageTargetBehaviour newTarget);
}
