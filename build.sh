#!/usr/bin/env bash
# Builds Mist, its example, the DICOMViewer and the tests, then runs the tests under Xvfb.
# It installs what a fresh Debian machine lacks (Mono, Xvfb, libgdiplus, the C compiler and the
# X11 headers of the Win32 stand-in) and exits non-zero on any failure.
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v xvfb-run >/dev/null || need+=(xvfb)
command -v xauth >/dev/null || need+=(xauth)
ldconfig -p | grep -q libgdiplus || need+=(libgdiplus)
if [ ${#need[@]} -gt 0 ]; then
  sudo=""; [ "$(id -u)" -eq 0 ] || sudo=sudo
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q "${need[@]}"
fi

dotnet build tests/Tests.csproj -nologo -v q
dotnet build 002_mist/example/MistExample.csproj -nologo -v q

runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none
