/*
 * Calltip switches covering whether calltips show, when they appear and where.
 */
namespace SydeLor.Configuration;

public interface ICalltipSettings
{
    CalltipsMode CalltipsMode { get; set; }
    CalltipPosition CalltipPosition { get; set; }
    bool ShowCalltips { get; set; }
}
