/*
 * Adds the parameter controller and its two back-end services to the DI container, all as scoped,
 * so each HTTP request gets its own instances.
 */
using BlazorParameter.Back.Services.Implementations;
using BlazorParameter.Back.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace BlazorParameter.AspNet.Extents
{
    public static class ServiceCollectionExtent
    {
        /// <summary>
        /// Call once at startup; it returns the same collection so further registrations can be
        /// chained.
        /// </summary>
        public static IServiceCollection RegisterBlazorParameterBackService(this IServiceCollection services)
        {
            // Inject controller as service
            services.AddScoped<BlazorParameterController>();

            // Register service
            services.AddScoped<IParameterBackService, ParameterBackService>();
            services.AddScoped<IParameterDocumentService, ParameterDocumentService>();
            return services;
        }
    }
}
