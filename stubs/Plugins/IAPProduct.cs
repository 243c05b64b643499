// Stand-in for the phone plugin layer's store product.
public class IAPProduct
{
    public eIAP id;

    public IAPProduct(eIAP id)
    {
        this.id = id;
    }
}
