/*
 * An empty class whose only member is a no-argument constructor.
 */
using System.Net.Sockets;

public class RemoteLogging  
{ 
    public RemoteLogging(){
    } 
}
