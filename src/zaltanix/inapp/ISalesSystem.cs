namespace zaltanix.inapp
{
    public interface ISalesSystem
    {
        /// <summary>
        /// Registers in the sales warehouse every sale of the dynamic model it does not hold yet.
        /// </summary>
        void RefreshWarehouses();
    }
}
