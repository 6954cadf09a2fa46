/// <summary>
/// Animator state that reacts to the skill events of the animation being played: start, each
/// hit frame, end, and the record-playback window.
/// </summary>
public interface IAnimationEventHandler
{
    void OnSkillStart(float _skillId);
    void OnSkillEvent(HitData _data);
    void OnSkillEnd();
    void StartRecordingPlay();
    void EndRecordingPlay();
}
