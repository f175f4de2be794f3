/*
 * Lists three ways of drawing repeated geometry, from vertex-fetch instancing down to neither
 * instancing nor state batching.
 */
namespace Megalopolis
{   
    public enum InstancingTechnique
    {
        VFetchInstancing,
        NoInstancing,
        NoInstancingOrStateBatching
    }
}
