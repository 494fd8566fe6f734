/*
 * The decoded drawing: the entities of the ENTITIES section in file order, the layer table and the
 * block definitions that INSERT entities refer to. The engine fills it; Dxf walks EntityContainer
 * to measure and draw.
 */
namespace Ixmebex.Dxf
{
    public class Model
    {
        public DL_EntityContainer EntityContainer { get; } = new DL_EntityContainer();
        public DL_LayerContainer LayerContainer { get; } = new DL_LayerContainer();
        public DL_BlockContainer BlockContainer { get; } = new DL_BlockContainer();
    }
}
