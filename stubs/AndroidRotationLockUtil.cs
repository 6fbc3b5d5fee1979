// Stand-in for the Android rotation-lock plug-in: this host has no auto-rotate setting, so it
// reports autorotation off, as in Unity's editor.
public static class AndroidRotationLockUtil
{
    public static bool AllowAutorotation()
    {
        return false;
    }
}
