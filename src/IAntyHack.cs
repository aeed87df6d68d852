using System.Runtime.CompilerServices;
using UnityEngine;


#pragma warning disable 618

// ReSharper disable CheckNamespace
// ReSharper disable CheckNamespace
// ReSharper disable ArrangeTypeModifiers
// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming
// ReSharper disable ArrangeStaticMemberQualifier
// ReSharper disable IntroduceOptionalParameters.Global
// ReSharper disable UnusedMember.Local
// ReSharper disable MemberCanBePrivate.Local
// ReSharper disable IdentifierTypo

// ReSharper disable CheckNamespace
// ReSharper disable CheckNamespace
// ReSharper disable ArrangeTypeModifiers
// ReSharper disable RedundantNameQualifier
// ReSharper disable InconsistentNaming
// ReSharper disable ArrangeStaticMemberQualifier
// ReSharper disable IntroduceOptionalParameters.Global
// ReSharper disable UnusedMember.Local
// ReSharper disable MemberCanBePrivate.Local
// ReSharper disable IdentifierTypo

// ReSharper disable InconsistentNaming
// ReSharper disable SuspiciousTypeConversion.Global
internal interface IAntyHack
{
    /// <summary>
    /// Takes no arguments, so each implementer must gather its own state to decide. A true result
    /// means tampering was detected.
    /// </summary>
    bool IsHacked();
}
