/*
 * Migration settings for SportCenterContext. Automatic migrations are off, and the context key
 * keeps this plug-in's migration history separate from other contexts' history.
 */
using System.Data.Entity.Migrations;

namespace Renravia.SportCenter.Data.Migrations
{
    public sealed class Configuration : DbMigrationsConfiguration<SportCenterContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
            ContextKey = "Renravia.SportCenter";
        }
    }
}
