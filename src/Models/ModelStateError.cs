namespace ElviLor.Web.Models;

/// <summary>One error recorded under a key of a model state; nothing reads its members yet.</summary>
public class ModelStateError
{
}
