// Stand-in for the Zenject asset: BindInfo (what one Bind<T>() call says).
using System;

namespace Zenject
{
    /// <summary>
    /// One binding: the contract type and id it answers, and where its object comes from.
    /// </summary>
    internal class BindInfo
    {
        internal Type contractType;
        internal object id;
        internal Type concreteType;
        internal object instance;
        internal bool hasInstance;
        internal bool isSingle;
    }
}
