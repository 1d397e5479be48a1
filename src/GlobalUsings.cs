// Usings that files of the first commit rely on without writing them.
global using System;
global using System.Collections.Generic;
global using System.Diagnostics;
global using System.Linq;
global using System.Threading.Tasks;
global using System.Runtime.Serialization;
global using System.Xml.Serialization;
global using Newtonsoft.Json;
global using ElviLor.Abstractions;
global using ElviLor.Abstractions.Types;
global using ElviLor.Identity.Extensions;
global using ElviLor.Models;
global using ElviLor.ViewModel;
global using System.Reflection;
