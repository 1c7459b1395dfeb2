/// <summary>
/// What a rewarded video is being watched for.
/// </summary>
public enum VIDEO_STATE
{
    NONE,
    CONTINUE
}
