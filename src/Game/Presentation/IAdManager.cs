/*
 * The ad manager contract; it requires only disposal.
 */
using System;

namespace Game.Presentation
{
    public interface IAdManager : IDisposable
    {
    }
}
