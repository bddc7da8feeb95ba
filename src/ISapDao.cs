/*
 * Declares one lookup that turns a product code string into a material number string.
 */
namespace DatabaseCore
{
    public interface ISapDao
    {
        string GetMaterialNo(string productCode);
    }
}
