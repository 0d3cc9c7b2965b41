# Sourced by test.sh, vrs-example.sh and care2-example.sh: installs what is missing, builds, and
# sets up the 32-bit mono that FoX.Care2 needs. Expects $top, the project's folder.

as_root() {
  if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi
}

# Installs the Debian packages given that are not installed yet.
install_packages() {
  local missing=() package
  for package in "$@"; do
    dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
  done
  [ ${#missing[@]} -eq 0 ] && return 0
  as_root apt-get update -q
  as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}"
}

# Mono with WCF and Windows Forms, Xvfb for Cursor.Current, gcc for the KfxConfigIO stand-in.
install_mono() {
  install_packages mono-devel libmono-system-servicemodel4.0a-cil libmono-system-servicemodel-web4.0-cil \
    libmono-system-windows-forms4.0-cil libgdiplus xvfb xauth gcc
}

# Builds the projects given, quietly unless one fails.
build() {
  local project log
  log=$(mktemp)
  for project in "$@"; do
    dotnet build "$top/$project" -nologo > "$log" 2>&1 || { cat "$log"; rm -f "$log"; return 1; }
  done
  rm -f "$log"
}

xunit_console() {
  echo "$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
}

mono32_dir="$top/.mono32"

mono32() {
  "$mono32_dir/usr/bin/mono-sgen" --config "$mono32_dir/config" "$@"
}

# A 32-bit mono runtime beside the 64-bit one, using its class libraries. Returns non-zero where
# none starts on this machine.
setup_mono32() {
  local arch download deb
  mono32 --version >/dev/null 2>&1 && return 0
  case "$(uname -m)" in
    x86_64) arch=i386 ;;
    aarch64) arch=armhf ;;
    *) return 1 ;;
  esac
  if ! dpkg --print-foreign-architectures | grep -qx "$arch"; then
    as_root dpkg --add-architecture "$arch"
    as_root apt-get update -q
  fi
  install_packages "libc6:$arch" "zlib1g:$arch" "libgssapi-krb5-2:$arch" || return 1
  download=$(mktemp -d)
  chmod 777 "$download"
  (cd "$download" && apt-get download -q "mono-runtime-sgen:$arch" "mono-runtime-common:$arch") || return 1
  rm -rf "$mono32_dir"
  for deb in "$download"/*.deb; do
    dpkg-deb -x "$deb" "$mono32_dir"
  done
  rm -rf "$download"
  sed "s|\$mono_libdir|$mono32_dir/usr/lib|g" "$mono32_dir/etc/mono/config" > "$mono32_dir/config"
  mono32 --version >/dev/null 2>&1
}
