namespace ElviLor.Web.Models.Base;

/// <summary>Base of the web layer's plain models.</summary>
[Serializable]
public abstract class BaseModel
{
    protected BaseModel()
    {
    }
}
