// Stand-in for Stan's Assets' event class: only a delegate in src/ names it.
namespace UnionAssets.FLE {
    public class CEvent {
    }
}
