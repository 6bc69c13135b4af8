// Stands in for Mandragora.Base, the maker's base library (only its SimpleAction delegate is used).
namespace Mandragora.Base
{
	public delegate void SimpleAction();
}
