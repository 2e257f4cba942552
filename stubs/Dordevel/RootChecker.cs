// Stand-in for the plugin's root check (RootChecker): this machine is not a rooted phone.
public static class RootChecker
{
    public static bool IsRootedDevice()
    {
        return false;
    }
}
