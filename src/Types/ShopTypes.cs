/*
 * Shop enums for currency, product kind and open state. ShopStates starts with None at 0, so an
 * unset state is distinct from Opened and Closed.
 */
namespace Types
{
    public enum ShopCurrency
    {
        Real,
        Gold
    }

    public enum ShopProduct
    {
        Gold,
        Energy
    }

    public enum ShopStates
    {
        None,
        Opened,
        Closed
    }
}
