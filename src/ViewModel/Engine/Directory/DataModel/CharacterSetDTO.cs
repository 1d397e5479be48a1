/*
 * Serializable data contract for a character set that keeps object references; it adds no members
 * to what NameValueModel supplies.
 */
using System;

using ElviLor.Models;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataModel
{
    [Serializable]
    [System.Runtime.Serialization.DataContract(IsReference = true, Namespace = "http://datacontracts.example/v1.0")]
    public class CharacterSetDTO : NameValueModel
    {
        public CharacterSetDTO() : base() { }
    }
}
