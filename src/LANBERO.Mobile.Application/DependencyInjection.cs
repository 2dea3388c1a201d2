/*
 * Adds the application layer to a service collection: MediatR scans this assembly, so each request
 * handler declared in it, such as the authentication handlers, is registered.
 */
using Microsoft.Extensions.DependencyInjection;

namespace LANBERO.Mobile.Application
{
    public static class DependencyInjection
    {
        /// <summary>
        /// Registers MediatR with this assembly's request handlers.
        /// </summary>
        public static IServiceCollection RegisterApplication(this IServiceCollection services)
        {
            return services.AddMediatR(configuration => configuration.RegisterServicesFromAssembly(typeof(DependencyInjection).Assembly));
        }
    }
}
