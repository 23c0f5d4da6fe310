#!/bin/sh
# Stand-in for the ActionCube game: prints its arguments and the last line of its autoexec config,
# where CubeMon injects the connect line, then exits.
echo "actioncube stand-in started with: $*"
tail -n 1 config/autoexec.cfg
echo
