/*
 * Groups merchant entries under a version number and a currency type string.
 */
using System.Collections.Generic;

public class MerchantPackage
{
    public int m_version;
    public string m_currencyType;
    public List<MerchantData> m_merchantData;

    public MerchantPackage()
    {
    }
}
