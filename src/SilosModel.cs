namespace zaltanix.idlechoco
{
    public class SilosModel
    {
        /// <summary>
        /// Number of silos built; each one stores silo_duration seconds of offline income.
        /// </summary>
        public int silos;
    }
}
