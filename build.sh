#!/usr/bin/env bash
# Builds Mist, its example, the DICOMViewer and the tests, then runs the tests under Xvfb.
# It installs what a fresh Debian machine lacks (Mono, Xvfb, libgdiplus, the C compiler and the
# X11 headers of the Win32 stand-in, and the XTest library that the tests press keys with) and
# exits non-zero on any failure.
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v xvfb-run >/dev/null || need+=(xvfb)
command -v xauth >/dev/null || need+=(xauth)
/sbin/ldconfig -p | grep -q libgdiplus || need+=(libgdiplus)
command -v gcc >/dev/null || need+=(gcc)
echo '#include <X11/Xlib.h>' | gcc -E - >/dev/null 2>&1 || need+=(libx11-dev)
/sbin/ldconfig -p | grep -q libXtst.so.6 || need+=(libxtst6)
if [ ${#need[@]} -gt 0 ]; then
  sudo=""; [ "$(id -u)" -eq 0 ] || sudo=sudo
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q "${need[@]}"
fi

# The Win32 stand-in of the viewer (stubs/win32), which DICOMViewer.exe.config maps the DLLs to.
gcc -shared -fPIC -O2 -o stubs/win32/libwin32.so stubs/win32/win32.c -lX11

dotnet build tests/Tests.csproj -nologo -v q
dotnet build Mist/example/MistExample.csproj -nologo -v q

runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow
