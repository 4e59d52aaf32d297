// Phone stand-in: plays the Android runtime's ResourceIdManager, which the Resource designer files of
// the Android head call. The stand-in phone has no Android resources, so there are no ids to update.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
