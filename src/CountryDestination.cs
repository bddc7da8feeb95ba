/*
 * An entity pairing a country with a plan location, keyed by Id.
 */
namespace DatabaseCore
{
    public class CountryDestination
    {
        public int Id { get; set; }
        public string Country { get; set; }
        public string PlanLocation { get; set; }
    }
}
