// Stand-in for UniRx (no registry serves it): Unit, the value of streams that carry no data.
namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();

        public override string ToString()
        {
            return "()";
        }
    }
}
