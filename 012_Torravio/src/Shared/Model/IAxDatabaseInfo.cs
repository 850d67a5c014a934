/*
 * Two small contracts: a database with its version, and a source of a database name.
 */
using System;

namespace Torravio.Shared.Model
{
    public interface IAxDatabaseContext
    {
        string Database { get; }
        Version Version { get; }
    }

    public interface IAxDatabaseNameProvider
    {
        string DatabaseName { get; }
    }
}
