namespace Firebase { }
