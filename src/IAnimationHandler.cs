/*
 * Lets a listener learn, through one callback, which named animation finished.
 */
using UnityEngine;

public interface IAnimationHandler {
    // 动画播放完成事件处理
    void OnAnimationFinish(string animation);
}
