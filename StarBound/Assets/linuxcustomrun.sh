#!/bin/sh
# Written beside the Starbound executable by the launcher: starts the game with the boot config
# the launcher generated for the chosen instance.
cd "$(dirname "$0")" || exit 1
LD_LIBRARY_PATH="./:$LD_LIBRARY_PATH" exec ./starbound -bootconfig mbinit.config "$@"
