/// <summary>
/// A named message with an optional type string and body, passed to commands and views. The shorter
/// constructors set the type to null, and the body as well when it is left out. Name is fixed once
/// built, while Body and Type can be reassigned. ToString writes each part and prints "null" for a
/// missing body or type.
/// </summary>
public class Message : IMessage
{
    private string m_name;
    private string m_type;
    private object m_body;

    public Message(string name) : this(name, null, null)
    {      
    }
    
    public Message(string name, object body) : this(name, null, body)
    {      
    }

    public Message(string name, string type, object body)
    {
        m_name = name;
        m_type = type;
        m_body = body;
    }

	public override string ToString () {
		string msg = "Notification Name: " + Name;
		msg += "\nBody:" + ((Body == null ) ?  "null" : Body.ToString()) ;
		msg += "\nType:" + ((Type == null ) ?  "null" : Type) ;
		return msg;
	}

    public virtual string Name 
    {
        get
        {
            return m_name;  
        }
    }

    public virtual object Body
    {
        get 
        { 
            return m_body; 
        }
        set 
        { 
            m_body = value; 
        }
    }

    public virtual string Type
    {
        get 
        { 
            return m_type; 
        }
        set 
        { 
            m_type = value; 
        }
    } 
}
