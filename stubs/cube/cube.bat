#!/bin/sh
# Stand-in for the Cube game: prints its arguments and the last line of its start map config, where
# CubeMon injects the connect line, then exits.
echo "cube stand-in started with: $*"
tail -n 1 packages/base/metl3.cfg
echo
