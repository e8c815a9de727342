// UniCloud 追蹤事件 (名稱即事件名)
public enum UniCloudType
{
    /// <summary>
    /// Implicit values run from 0, initialize, upward in listed order.
    /// </summary>
    initialize,
    signin,
    registration,
    role_create,
    role_levelup,
    partner_create,
    logout,
    obtain_coin,
    consume_coin,
    purchase_coin,
    get_equipment,
    equipment_advanced,
    equipment_strengthen,
}
