/*
 * Internal record carrying a single backend URL as an unparsed string.
 */
namespace WelriTia.Shared.Infrastructure.Fabric.Models;

record ClusterResponse(string BackendUrl);
