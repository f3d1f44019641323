/*
 * Receives socket models through a virtual Receive hook that does nothing unless a subclass
 * overrides it.
 */
using UnityEngine;

public class CenterHandler
{
    public virtual void Receive(SocketModel model) { }
}
