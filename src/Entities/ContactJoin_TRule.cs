/*
 * Serializable save rule that carries a single Ids string.
 */
namespace Briraria.Delo96.Api.Entities;

using System;
using Briraria.Delo.Common;

[Serializable]
public class ContactJoin_TRule : SaveRule
{
    public string Ids { get; set; }
}
