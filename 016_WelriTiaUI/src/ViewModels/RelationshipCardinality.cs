/*
 * The four cardinality combinations a relationship can have.
 */
using WelriTia.TOMWrapper;

namespace WelriTia.UI.ViewModels
{
  enum RelationshipCardinality
  {
    ManyToOne,
    OneToOne,
    OneToMany,
    ManyToMany
  }
}
