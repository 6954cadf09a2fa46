/*
 * Base class for managers, joining Base with IManager.
 */
using UnityEngine;  



public class Manager : Base,IManager  
{ 
    public Manager()
    {
      
    }
}
