/*
 * Internal record wrapping one TDS endpoint, kept as a plain string.
 */
namespace WelriTia.Shared.Infrastructure.Fabric.Models;

record DwProperties(string TdsEndpoint);
