# The one place that sets the port the site answers on (127.0.0.1), read by start.sh and test.sh.
PORT=8080
