// Stand-in for DevExpress.XtraPrinting.Native.BrickFactory (DevExpress isn't served): makes bricks by
// their registered type name.
using System.Collections.Generic;

namespace DevExpress.XtraPrinting.Native
{
    public interface IBrickFactory
    {
        Brick CreateBrick();
    }

    public class DefaultBrickFactory<T> : IBrickFactory where T : Brick, new()
    {
        public Brick CreateBrick() => new T();
    }

    public static class BrickFactory
    {
        private static readonly Dictionary<string, IBrickFactory> factories = new Dictionary<string, IBrickFactory>();

        public static void RegisterFactory(string brickType, IBrickFactory factory) => factories[brickType] = factory;

        public static Brick CreateBrick(string brickType) => factories.TryGetValue(brickType, out var f) ? f.CreateBrick() : null;
    }
}
