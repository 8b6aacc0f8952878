using UnityEngine;

#if UNITY_ANDROID
public enum ToastType
{
    TOAST_MidTranslation = 0,
}
#endif
