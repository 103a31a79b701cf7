/*
 * Adds no members; it only links cAppUrls to cCommandParams in the inheritance chain.
 */
using Microsoft.Win32;
using MeldeRix.Engine.Base;

namespace MeldeRix.Engine
{
    public class cAppTrackingUrls : cCommandParams
    {
    }
}
