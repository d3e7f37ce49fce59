// Namespaces that first-commit files import (ServiceProviderExtensions.cs, DiagramItemHelper.cs, ApplicationStartupTelemetry.cs) while
// using none of their types; declared empty so the using directives resolve.
namespace WelriTia.TOMWrapper.Analysis { }
namespace WelriTia.TOMWrapper.DaxLib { }
namespace WelriTia.TOMWrapper.PowerBI.ThirdParty.Managers { }
namespace WelriTia.TOMWrapper.Diagram { }
namespace WelriTia.ExpressionServices { }
namespace WelriTia.UI.Actions { }
namespace WelriTia.UI.Actions.Core { }
namespace WelriTia.UI.ContextProviders { }
namespace WelriTia.UI.Forms { }
namespace WelriTia.UI.XmlaTrace { }
namespace WelriTia.UI.ViewModels { }
namespace WelriTia.Licensing.Client.Models.ActivationModels { }
