# Sourced by start.sh and test.sh (as root): installs Debian's Mono and Xvfb where missing, starts
# an Xvfb when no DISPLAY is set, and makes the network namespace xmnet, whose default route is
# the loopback, so that the program's broadcasts never leave this machine.
set -e
pakete="mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb net-tools"
if ! dpkg -s $pakete >/dev/null 2>&1; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y $pakete
fi
if [ -z "$DISPLAY" ]; then
	export DISPLAY=:99
	# Xvfb writes the display's number to -displayfd once it takes connections. It replaces a lock
	# and socket left from an earlier boot, and ends at once when a server runs on :99 already.
	read -r _ < <(exec Xvfb :99 -screen 0 1024x768x24 -displayfd 1 2>/dev/null) || true
fi
ip netns list | grep -qw xmnet || ip netns add xmnet
ip -n xmnet link set lo up
ip -n xmnet route replace default dev lo
# Mono maps the program's StartupPath + @"\Konfigurator.cfg" to Konfigurator.cfg beside the exe.
export MONO_IOMAP=all
