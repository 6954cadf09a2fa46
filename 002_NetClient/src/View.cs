/*
 * Base view whose OnMessage ignores every message until overridden.
 */
using UnityEngine;  

  
public class View : Base,IView  
{
    public View()
    {
        
    }
    
    public virtual void OnMessage(IMessage message)
    {
        
    }
}
