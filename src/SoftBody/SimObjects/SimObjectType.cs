/*
 * Marks a soft-body simulation object as passive or active, with the values 0 and 1.
 */
namespace Megalopolis.SoftBody.SimObjects
{
    public enum SimObjectType
    {
        PASSIVE,
        ACTIVE
    };
}
