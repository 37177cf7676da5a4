using System.Text.RegularExpressions;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A country or region of an address.
    /// </summary>
    [Component]
    public class CountryRegion : EntityBase
    {
        public virtual string Name { get; set; }
    }

    [Component]
    public class CountryRegionRepository : RepositoryBase<CountryRegion>
    {
        public CountryRegionRepository(IDataRepository dataRepository) : base(dataRepository) { }
    }

    /// <summary>
    /// Satisfied by an e-mail address of the form name@domain (or by no address, when allowed).
    /// </summary>
    public class ValidEmailSpecification
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+$");
        private readonly bool _allowEmpty;

        public ValidEmailSpecification(bool allowEmpty)
        {
            _allowEmpty = allowEmpty;
        }

        public bool IsSatisfiedBy(string email)
        {
            return string.IsNullOrEmpty(email) ? _allowEmpty : EmailPattern.IsMatch(email);
        }
    }
}
