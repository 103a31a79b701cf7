namespace MeldeRix.Engine.Upgrader
{
    /// <summary>
    /// Numbers are explicit, so reordering members keeps their values. None = 0 is also the default
    /// of an unset field.
    /// </summary>
    public enum eUpgradeType
    {
        None = 0,
        ApplicationUpdate = 1,
        AppMandatoryUpdate = 2,
        AppOpenInUrl = 3,
        DataBaseUpdate = 4,
        OfferNotification = 5,
        Phone = 6,
        AppOfferUpdate = 7
    }
}
