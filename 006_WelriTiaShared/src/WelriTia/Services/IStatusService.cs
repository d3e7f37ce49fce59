/*
 * Holds status text per area; StatusBpa has only a setter, so it can't be read back.
 */
namespace WelriTia.Services;

internal interface IStatusService
{
     string Status { get; set; }
     string StatusBpa { set; }
     string StatusConnection { get; set; }
     string StatusEditor { get; set; }
     string StatusSelection { get; set; }
}
