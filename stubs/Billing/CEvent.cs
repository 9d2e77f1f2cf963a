// Stand-in for the store plug-in's event object (UnionAssets.FLE.CEvent) handed to listeners.
namespace UnionAssets.FLE
{
    public class CEvent
    {
        public object data;
    }
}
