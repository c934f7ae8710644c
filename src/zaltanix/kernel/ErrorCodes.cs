namespace zaltanix.kernel
{
    /// <summary>
    /// Why a server call failed; the server answers these by name.
    /// </summary>
    public enum ErrorCodes
    {
        ConnectionError,
        UnknownCall,
        UserNotFound,
        ErrorDownloadingGameData,
        SocialNetworkLinkDoesNotExist,
        InAppNotFound,
        SaleNotFound,
        QuestNotClaimable,
        ItemNotOwned
    }
}
