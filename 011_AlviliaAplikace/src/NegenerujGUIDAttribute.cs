/*
 * Declares an empty marker attribute that carries no data of its own.
 */
namespace Alvilia.Aplikace;

using System;

public class NegenerujGUIDAttribute : Attribute { }
