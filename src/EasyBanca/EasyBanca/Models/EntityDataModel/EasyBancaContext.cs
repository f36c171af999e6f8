/*
 * Exposes four entity sets through an Entity Framework context and registers SQLite as its
 * provider, installing the factory and provider services under the "System.Data.SQLite" name and
 * then acting as the factory resolver.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace EasyBanca.Models.EntityDataModel
{
    public class EasyBancaContext : DbContext
    {
        public DbSet<Materia> Materia { get; set; }
        public DbSet<Estado> Estado { get; set; }
        public DbSet<Cidade> Cidade { get; set; }
        public DbSet<Usuario> Usuario { get; set; }
    }

    // The database is SQLite (App_Data/EasyBanca.db): System.Data.SQLite hands EF no provider factory by itself.
    public class EasyBancaConfiguration : DbConfiguration, IDbProviderFactoryResolver
    {
        public EasyBancaConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderFactoryResolver(this);
        }

        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            // SQLite connections get the SQLite factory directly; any other connection type falls
            // back to the DbProviderFactories lookup.
            return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
        }
    }
}
