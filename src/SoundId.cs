/// <summary>
/// Id of an entity's audio source in EntityView.AudioSourcesMapping.
/// </summary>
public enum SoundId
{
    Move
}
