/*
 * Enumerates seven kinds of building or object, each in small, medium and big sizes, with the
 * values 0 through 20.
 */
namespace Megalopolis
{
    public enum ParticleBuilding
    {
        HouseSmall,
        HouseMedium,
        HouseBig,

        ConsumeFactorySmall,
        ConsumeFactoryMedium,
        ConsumeFactoryBig,

        NuclearPowerplantSmall,
        NuclearPowerplantMedium,
        NuclearPowerplantBig,

        CoalPowerplantSmall,
        CoalPowerplantMedium,
        CoalPowerplantBig,

        GasPowerplantSmall,
        GasPowerplantMedium,
        GasPowerplantBig,

        SlumsSmall,
        SlumsMedium,
        SlumsBig,

        TreesSmall,
        TreesMedium,
        TreesBig,

        /// <summary>
        /// Its value is 21, equal to the number of entries before it.
        /// </summary>
        ParticleBuildingEnd
    }
}
