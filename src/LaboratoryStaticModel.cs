namespace zaltanix.idlechoco
{
    /// <summary>
    /// The laboratory a farm's scientists work in. CharacterSystem only hands it around.
    /// </summary>
    public class LaboratoryStaticModel
    {
    }
}
