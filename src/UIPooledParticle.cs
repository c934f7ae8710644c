namespace zaltanix.idlechoco
{
    /// <summary>
    /// A pooled interface effect; like PooledParticle, but it goes back to the widget pool.
    /// </summary>
    public class UIPooledParticle : PooledParticle
    {
        protected override void ReturnToPool()
        {
            WidgetPool.instance.unloadObject(gameObject);
        }
    }
}
